/*
 * Removes an existing fleet–activity link for a DescadastrarFrotaAtividade command. Handle
 * rebuilds the composite identity from the command's two ids and restores the link from the
 * repository. It returns FrotaAtividadeNaoEncontrado when the repository yields null. When the
 * link exists it is removed inside a unit of work begun and committed around the Remover call, and
 * FrotaAtividadeDescadastrado is returned with the ids exactly as sent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoFrotaAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade.Eventos;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Application;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.FrotasAtividade
{
    internal sealed class CasoUsoDescadastrarFrotaAtividade : CommandHandler<DescadastrarFrotaAtividade>
    {
        private readonly Bus bus;
        private readonly RepositorioFrotaAtividade repositorioFrotaAtividade;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarFrotaAtividade(Bus bus, RepositorioFrotaAtividade repositorioFrotaAtividade, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioFrotaAtividade = repositorioFrotaAtividade;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarFrotaAtividade request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeFrotaAtividade(new IdentidadeFrota(request.Frota), new IdentidadeAtividade(request.Atividade));
            // The lookup runs before any unit of work is created, so a missing link returns
            // without Create ever being called.
            var frotaAtividade = await repositorioFrotaAtividade.Restaurar(identidade, cancellationToken);
            if (frotaAtividade == null) return Resultado.Evento(new FrotaAtividadeNaoEncontrado(request.Frota, request.Atividade));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();

                // Remover takes the restored aggregate rather than only its identity, and writes
                // through the unit of work's context so the deletion is part of the committed
                // transaction.
                await repositorioFrotaAtividade.Remover(frotaAtividade, unitOfWork.Context);

                unitOfWork.Commit();
            }
            return Resultado.Evento(new FrotaAtividadeDescadastrado(request.Frota, request.Atividade));
        }
    }
}
