/*
 * Renames a work front. It loads the aggregate by the request's identity and asks it to take the
 * new name. It saves the aggregate in its own unit of work only when the name really changed and
 * no other work front uses that name. Every outcome comes back as a list of event messages, not as
 * an exception: not found, no event, duplicate name, or renamed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Eventos = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.FrentesTrabalho
{
    internal sealed class CasoUsoAlterarNomeFrenteTrabalho : CommandHandler<AlterarNomeFrenteTrabalho>
    {
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeFrenteTrabalho(RepositorioFrenteTrabalho repositorioFrenteTrabalho,
                                                UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeFrenteTrabalho request, CancellationToken cancellationToken)
        {
            FrenteTrabalho frenteTrabalho = await repositorioFrenteTrabalho.Restaurar(new IdentidadeFrenteTrabalho(request.Identidade), cancellationToken).NoSync();
            if (frenteTrabalho == null) return Resultado.Evento(new Eventos.FrenteTrabalhoNaoEncontrada(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            DomainEventCollection eventos = frenteTrabalho.AlterarNome(nomeEntidade);
            // Testing for no change before the name lookup means a request that repeats the
            // current name ends here with no event and never reaches NomeExiste.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The aggregate has already been changed in memory by this point. Returning early
            // leaves it unsaved, so the rename only takes effect once this check passes.
            bool nomeFrenteTrabalhoFoiEncontrado = await repositorioFrenteTrabalho.NomeExiste(nomeEntidade, cancellationToken).NoSync();
            if (nomeFrenteTrabalhoFoiEncontrado) return Resultado.Evento(new Eventos.NomeFrenteTrabalhoJaExiste(nomeEntidade.Valor));

            // Begin, Salvar and Commit run in that order on the same unit of work. If Salvar
            // throws, Commit is skipped and the using block still disposes the unit of work.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrenteTrabalho.Salvar(frenteTrabalho, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new Eventos.NomeFrenteTrabalhoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
