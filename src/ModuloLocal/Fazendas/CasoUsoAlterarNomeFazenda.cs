/*
 * Renames a farm by restoring its aggregate from the repository, asking the aggregate to take the
 * new name, checking that no farm already uses that name, and saving inside a unit of work. Every
 * outcome is returned as an event message: farm not found, name already in use, an empty result
 * when the aggregate reports no change, or the rename event. The aggregate is changed before the
 * uniqueness query runs, so an unchanged name returns early and never reaches that query.
 */
using System;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Infrastructure.DependencyInversion.AutoRegistration;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas {
    [ServiceRegistration(typeof(CommandHandler<AlterarNomeFazenda>))]
    internal sealed class CasoUsoAlterarNomeFazenda : CommandHandler<AlterarNomeFazenda> {
        private readonly RepositorioFazenda repositorioFazenda;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeFazenda(RepositorioFazenda repositorioFazenda, UnitOfWorkFactory unitOfWorkFactory) {
            this.repositorioFazenda = repositorioFazenda;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(AlterarNomeFazenda request, System.Threading.CancellationToken cancellationToken) {
            Fazenda fazenda = await repositorioFazenda.Restaurar(new IdentidadeFazenda(request.Identidade), cancellationToken).NoSync();
            // A null restore result ends the command with a not-found event and no further
            // repository calls.
            if (fazenda == null) return Resultado.Evento(new FazendaNaoEncontrada(request.Identidade));

            NomeEntidade novoNome = new NomeEntidade(request.NovoNome);
            DomainEventCollection eventos = fazenda.AlterarNome(novoNome);
            // When the aggregate reports no change, nothing is saved and no event is returned;
            // this return comes before the duplicate-name lookup.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // If the name is taken, the in-memory change made above is simply discarded, because
            // Salvar is never reached.
            bool nomeJaExiste = await repositorioFazenda.NomeExiste(novoNome, cancellationToken).NoSync();
            if (nomeJaExiste) return Resultado.Evento(new NomeFazendaJaExiste(novoNome.Valor));

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken)) {
                // Begin is awaited before Salvar uses unitOfWork.Context; Commit follows the save,
                // and the success event is built only after the using block has disposed the unit
                // of work.
                await unitOfWork.Begin().NoSync();
                await repositorioFazenda.Salvar(fazenda, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event carries the raw request values, not the NomeEntidade wrapper.
            return Resultado.Evento(new NomeFazendaAlterado(request.Identidade, request.NovoNome));
        }
    }
}
