/*
 * Registers a link between a fleet and an activity in response to a CadastrarFrotaAtividade
 * command. The public Handle turns the command's integer ids into typed identities. It then asks
 * PreValidacao whether both the activity and the fleet exist, and stops with a not-found event if
 * either is missing. Otherwise the private Handle builds the FrotaAtividade aggregate from the
 * combined identity, adds it through the repository inside a unit of work, commits, and returns a
 * FrotaAtividadeCadastrado event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoFrotaAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.FrotasAtividade
{
    internal sealed class CasoUsoCadastrarFrotaAtividade : CommandHandler<CadastrarFrotaAtividade>
    {
        private readonly RepositorioFrotaAtividade repositorioFrotaAtividade;
        private readonly RepositorioAtividade repositorioAtividade;
        private readonly RepositorioFrota repositorioFrota;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarFrotaAtividade(RepositorioFrotaAtividade repositorioFrotaAtividade, RepositorioAtividade repositorioAtividade, RepositorioFrota repositorioFrota, UnitOfWorkFactory unitOfWorkFactory) =>
            (this.repositorioFrotaAtividade, this.repositorioAtividade, this.repositorioFrota, this.unitOfWorkFactory) = (repositorioFrotaAtividade, repositorioAtividade, repositorioFrota, unitOfWorkFactory);

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrotaAtividade request, CancellationToken cancellationToken)
        {
            // The command's ids arrive as plain ints; Atributos converts them once, so validation
            // and persistence work on the same identity values.
            var atributos = new Atributos(request.Frota, request.Atividade);

            var erros = await PreValidacao(atributos, cancellationToken);
            // A non-null result from PreValidacao is the not-found event and becomes the handler's
            // outcome; null means both checks passed and the link may be written.
            if (erros != null) return erros;

            var identidade = new IdentidadeFrotaAtividade(atributos.Frota, atributos.Atividade);
            return await Handle(identidade, cancellationToken);
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            // The activity is checked first, so when both ids are unknown only
            // AtividadeNaoEncontrada is returned and the fleet lookup is never made.
            var atividadeFoiEncontrada = await repositorioAtividade.Existe(atributos.Atividade, cancellationToken);
            if (!atividadeFoiEncontrada) return Resultado.Evento(new AtividadeNaoEncontrada(atributos.Atividade.Valor));

            var frotaFoiEncontrada = await repositorioFrota.Existe(atributos.Frota, cancellationToken);
            if (!frotaFoiEncontrada) return Resultado.Evento(new FrotaNaoEncontrada(atributos.Frota.Valor));

            // Success is signalled by null, not by an empty sequence, because the caller tests for
            // null.
            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeFrotaAtividade identidade, CancellationToken cancellationToken)
        {
            var frotaAtividade = new FrotaAtividade(identidade);
            // Adicionar receives the unit of work's context, so the insert belongs to the
            // transaction opened by Begin. If it throws, Commit is skipped and the exception
            // leaves Handle once the using block has disposed the unit of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();

                await repositorioFrotaAtividade.Adicionar(frotaAtividade, unitOfWork.Context);

                unitOfWork.Commit();
            }
            // The event lists the activity id before the fleet id, the reverse of the order used
            // by the identity's constructor.
            return Resultado.Evento(new FrotaAtividadeCadastrado(frotaAtividade.Identidade.Atividade.Valor, frotaAtividade.Identidade.Frota.Valor));
        }

        private readonly struct Atributos
        {
            public readonly IdentidadeAtividade Atividade;
            public readonly IdentidadeFrota Frota;

            /// <summary>
            /// Parameters come fleet first, activity second, matching how the public Handle passes
            /// request.Frota and request.Atividade.
            /// </summary>
            public Atributos(int frota, int atividade)
            {
                Atividade = new IdentidadeAtividade(atividade);
                Frota = new IdentidadeFrota(frota);
            }
        }
    }
}
