/*
 * Removes a company after two checks: it must exist, and a bus query summing whatever still
 * references it must not return a positive total. The existence check runs first, so an unknown
 * company yields EmpresaNaoEncontrada without the reference query being sent. Only when both
 * checks pass is a unit of work opened to remove the restored instance.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;




namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Empresas {
    internal sealed class CasoUsoDescadastrarEmpresa : CommandHandler<DescadastrarEmpresa> {
        private readonly Bus bus;

        private readonly RepositorioEmpresa repositorioEmpresa;

        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarEmpresa(Bus bus,
            RepositorioEmpresa repositorioEmpresa,
            UnitOfWorkFactory unitOfWorkFactory) {
            this.bus = bus;
            this.repositorioEmpresa = repositorioEmpresa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarEmpresa request, CancellationToken cancellationToken) {
            var identidade = new IdentidadeEmpresa(request.Identidade);

            // A null result here means the company is unknown, and that is reported before any
            // reference counting.
            var empresa = await repositorioEmpresa.Restaurar(identidade, cancellationToken).NoSync();

            if (empresa == null) return Resultado.Evento(new EmpresaNaoEncontrada(request.Identidade));

            var referenciasEmpresa = await CalcularReferenciasEmpresa(identidade, cancellationToken).NoSync();
            // Any positive total blocks removal. For example, a total of 3 yields
            // NaoPermitidoDescadastrarEmpresaComSubordinados. A total of zero or less lets removal
            // continue.
            if (referenciasEmpresa.Total > 0) {
                return Resultado.Evento(new NaoPermitidoDescadastrarEmpresaComSubordinados(identidade.Valor));
            }

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken)) {
                await unitOfWork.Begin().NoSync();
                // The restored instance itself is passed for removal, not just its identity.
                await repositorioEmpresa.Remover(empresa, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new EmpresaDescadastrada(request.Identidade));
        }

        /// <summary>
        /// Sends ObterSomaReferenciasEmpresa on the bus with the raw identity value and returns the
        /// task unawaited, so the caller awaits it.
        /// </summary>
        private Task<SomaReferenciasEmpresa> CalcularReferenciasEmpresa(IdentidadeEmpresa identidade, CancellationToken cancellationToken) {
            return bus.Send(new ObterSomaReferenciasEmpresa(identidade.Valor), cancellationToken);
        }
    }
}
